/*
 * Builds the row for the DeviceTouchScreenUserInterface table from a touchscreen interface object,
 * using the same lazily created single writer as the other writers here. Instance hands out the
 * one writer, and SQLiteTable fixes the table. GetDataDictionary maps eighteen properties onto
 * column names: identity and parent links, component numbers, backlight and LED levels, timeouts,
 * click level and the theme. A non-matching or null object gives an empty dictionary.
 */
namespace Belridor.Gulliver.SQLiteDataWriters
{
    using Belridor.Gulliver.DataProviderObjects;
    using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
    using System.Collections.Generic;

    /// <summary>
    /// Represents the Device Touch Screen User Interface SQLite Data Writer.
    /// </summary>
    public class DeviceTouchScreenUserInterfaceSQLiteDataWriter : SQLiteDataWriterBase
    {
        /// <summary>
        /// The DeviceTouchScreenUserInterfaceSQLiteDataWriter instance.
        /// </summary>
        private static DeviceTouchScreenUserInterfaceSQLiteDataWriter instance;

        /// <summary>
        /// The object lock used to make the class instance thread safe.
        /// </summary>
        private static readonly object objectLock = new object();

        /// <summary>
        /// Gets the singleton instance of the DeviceTouchScreenUserInterfaceSQLiteDataWriter class.
        /// </summary>
        public static DeviceTouchScreenUserInterfaceSQLiteDataWriter Instance
        {
            get
            {
                // Once instance is set this test is true for every later call, so the lock is only
                // taken while the writer may still be missing.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        // Second check under objectLock: two threads that both saw null on the
                        // outer test enter the lock one after the other, and only the first may
                        // construct the writer.
                        if (instance == null)
                        {
                            instance = new DeviceTouchScreenUserInterfaceSQLiteDataWriter();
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
                return SQLiteDBInfo.SQLiteTables.DeviceTouchscreenUi;
            }
        }

        /// <summary>
        /// Gets the SQLite parameter dictionary from the data object.
        /// </summary>
        /// <param name="dataObject">The data object.</param>
        /// <returns>A parameter dictionary containing parameter name-value pairs.</returns>
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // Null or any type other than DeviceTouchScreenUserInterfaceData gives null here, so
            // the method returns an empty dictionary rather than throwing.
            DeviceTouchScreenUserInterfaceData touchscreenUserInterface = dataObject as DeviceTouchScreenUserInterfaceData;
            Dictionary<string, object> dataDictionary = new Dictionary<string, object>();
            if (touchscreenUserInterface != null)
            {
                // The first five keys (ObjectId, ParentId, ParentType, ETag, SortOrder) follow the
                // same layout as the firmware schedule, display and dim curve writers. Each key is
                // the column member's ToString() text, and Dictionary.Add throws ArgumentException
                // if two columns ever produced the same text.
                dataDictionary.Add(DeviceTouchScreenUserInterfaceTableColumns.ObjectId.ToString(), touchscreenUserInterface.ObjectID);
                dataDictionary.Add(DeviceTouchScreenUserInterfaceTableColumns.ParentId.ToString(), touchscreenUserInterface.ParentID);
                dataDictionary.Add(DeviceTouchScreenUserInterfaceTableColumns.ParentType.ToString(), touchscreenUserInterface.ParentType);
                dataDictionary.Add(DeviceTouchScreenUserInterfaceTableColumns.ETag.ToString(), touchscreenUserInterface.Etag);
                dataDictionary.Add(DeviceTouchScreenUserInterfaceTableColumns.SortOrder.ToString(), touchscreenUserInterface.SortOrder);
                dataDictionary.Add(DeviceTouchScreenUserInterfaceTableColumns.DeviceComponentNumber.ToString(), touchscreenUserInterface.DeviceComponentNumber);
                dataDictionary.Add(DeviceTouchScreenUserInterfaceTableColumns.CommMasterComponentNumber.ToString(), touchscreenUserInterface.CommMasterComponentNumber);
                dataDictionary.Add(DeviceTouchScreenUserInterfaceTableColumns.CommMasterDeviceId.ToString(), touchscreenUserInterface.CommMasterDeviceID);
                dataDictionary.Add(DeviceTouchScreenUserInterfaceTableColumns.Name.ToString(), touchscreenUserInterface.Name);
                dataDictionary.Add(DeviceTouchScreenUserInterfaceTableColumns.WakeAreaId.ToString(), touchscreenUserInterface.WakeAreaID);
                dataDictionary.Add(DeviceTouchScreenUserInterfaceTableColumns.TimeoutPageId.ToString(), touchscreenUserInterface.TimeoutPageID);
                // Active and inactive backlight and LED levels are stored as two separate column
                // pairs, each value passed through unchanged with no range check here.
                dataDictionary.Add(DeviceTouchScreenUserInterfaceTableColumns.ActiveBacklight.ToString(), touchscreenUserInterface.ActiveBacklight);
                dataDictionary.Add(DeviceTouchScreenUserInterfaceTableColumns.InactiveBacklight.ToString(), touchscreenUserInterface.InactiveBacklight);
                dataDictionary.Add(DeviceTouchScreenUserInterfaceTableColumns.ActiveLedIntensity.ToString(), touchscreenUserInterface.ActiveLedIntensity);
                dataDictionary.Add(DeviceTouchScreenUserInterfaceTableColumns.InactiveLedIntensity.ToString(), touchscreenUserInterface.InactiveLedIntensity);
                dataDictionary.Add(DeviceTouchScreenUserInterfaceTableColumns.StandByTimeout.ToString(), touchscreenUserInterface.StandByTimeout);
                dataDictionary.Add(DeviceTouchScreenUserInterfaceTableColumns.AudibleClickLevel.ToString(), touchscreenUserInterface.AudibleClickLevel);
                // Values are stored as object exactly as read, so the types the database receives
                // follow the property types of DeviceTouchScreenUserInterfaceData.
                dataDictionary.Add(DeviceTouchScreenUserInterfaceTableColumns.ThemeID.ToString(), touchscreenUserInterface.ThemeID);
            }

            return dataDictionary;
        }
    }
}
