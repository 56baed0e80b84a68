/*
 * Writes DMX control station devices by reusing the control station writer's row, dropping one
 * column and storing the result in the DMXControlStationDevice table. Instance creates this
 * writer's own singleton under the base class's objectLock, and SQLiteTable redirects the table
 * name.
 */
namespace Belridor.Gulliver.SQLiteDataWriters
{
    using Belridor.Gulliver.DataProviderObjects;
    using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
    using System.Collections.Generic;

    /// <summary>
    /// Represents the DMXControlStationDevice SQLite Data Writer.
    /// </summary>
    public class DMXControlStationDeviceSQLiteDataWriter : ControlStationDeviceSQLiteDataWriter
    {
        /// <summary>
        /// The DMXControlStationDeviceSQLiteDataWriter instance.
        /// </summary>
        private static DMXControlStationDeviceSQLiteDataWriter instance;

        /// <summary>
        /// Gets the singleton instance of the DMXControlStationDeviceSQLiteDataWriter class.
        /// </summary>
        public static DMXControlStationDeviceSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    // Locks on the base class's objectLock, so this creation is serialized with
                    // anything else that locks ControlStationDeviceSQLiteDataWriter.objectLock.
                    lock (ControlStationDeviceSQLiteDataWriter.objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new DMXControlStationDeviceSQLiteDataWriter();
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
                return SQLiteDBInfo.SQLiteTables.DmxCsd;
            }
        }

        /// <summary>
        /// Gets the SQLite parameter dictionary from the data object.
        /// </summary>
        /// <param name="dataObject">The data object.</param>
        /// <returns>A parameter dictionary containing parameter name-value pairs.</returns>
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // The base writer builds the full control station row; this override then takes out
            // the CalenderDate entry, so the DMX row has every base column except that one.
            Dictionary<string, object> dataDictionary = base.GetDataDictionary(dataObject);
            // Dictionary.Remove returns false instead of throwing when the key is absent, so a row
            // without CalenderDate passes through unchanged.
            dataDictionary.Remove(ControlStationDeviceTableColumns.CalenderDate.ToString());
            return dataDictionary;
        }
    }
}
