/*
 * Builds the Display table row from a display object, through the single writer handed out by
 * Instance. SQLiteTable names the table, and GetDataDictionary maps twelve properties: the shared
 * identity and parent columns, the device and comm master component numbers, the comm master
 * device id, SetPointDisplayTimeout, DisplayTemperature, RefLedID and DisplayType.
 */
namespace Belridor.Gulliver.SQLiteDataWriters
{
    using Belridor.Gulliver.DataProviderObjects;
    using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
    using System.Collections.Generic;

    /// <summary>
    /// Represents the Dispaly SQLite Data Writer.
    /// </summary>
    public class DisplaySQLiteDataWriter : SQLiteDataWriterBase
    {
        /// <summary>
        /// The DisplaySQLiteDataWriter instance.
        /// </summary>
        private static DisplaySQLiteDataWriter instance;

        /// <summary>
        /// The object lock used to make the class instance thread safe.
        /// </summary>
        private static readonly object objectLock = new object();

        /// <summary>
        /// Gets the singleton instance of the DisplaySQLiteDataWriter class.
        /// </summary>
        public static DisplaySQLiteDataWriter Instance
        {
            get
            {
                // Lock-free fast path for every call once the writer has been created.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        // Checked again while holding objectLock, since another thread may have
                        // created the writer between the outer test and acquiring the lock.
                        if (instance == null)
                        {
                            instance = new DisplaySQLiteDataWriter();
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
                return SQLiteDBInfo.SQLiteTables.Display;
            }
        }

        /// <summary>
        /// Gets the SQLite parameter dictionary from the data object.
        /// </summary>
        /// <param name="dataObject">The data object.</param>
        /// <returns>A parameter dictionary containing parameter name-value pairs.</returns>
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // A null argument or any non-DisplayData object leaves displayData null, and the empty
            // dictionary is returned.
            DisplayData displayData = dataObject as DisplayData;
            Dictionary<string, object> dataDictionary = new Dictionary<string, object>();
            if (displayData != null)
            {
                dataDictionary.Add(DisplayTableColumns.ObjectID.ToString(), displayData.ObjectID);
                dataDictionary.Add(DisplayTableColumns.ParentID.ToString(), displayData.ParentID);
                dataDictionary.Add(DisplayTableColumns.ParentType.ToString(), displayData.ParentType);
                dataDictionary.Add(DisplayTableColumns.Etag.ToString(), displayData.Etag);
                dataDictionary.Add(DisplayTableColumns.SortOrder.ToString(), displayData.SortOrder);
                // These three keys have the same names as in the touchscreen writer, and each is
                // taken from the DisplayData property of the same name.
                dataDictionary.Add(DisplayTableColumns.DeviceComponentNumber.ToString(), displayData.DeviceComponentNumber);
                dataDictionary.Add(DisplayTableColumns.CommMasterComponentNumber.ToString(), displayData.CommMasterComponentNumber);
                dataDictionary.Add(DisplayTableColumns.CommMasterDeviceID.ToString(), displayData.CommMasterDeviceID);
                dataDictionary.Add(DisplayTableColumns.SetPointDisplayTimeout.ToString(), displayData.SetPointDisplayTimeout);
                dataDictionary.Add(DisplayTableColumns.DisplayTemperature.ToString(), displayData.DisplayTemperature);
                // RefLedID and DisplayType are stored as given; no conversion or range check
                // happens before the value goes into the dictionary.
                dataDictionary.Add(DisplayTableColumns.RefLedID.ToString(), displayData.RefLedID);
                dataDictionary.Add(DisplayTableColumns.DisplayType.ToString(), displayData.DisplayType);
            }

            return dataDictionary;
        }
    }
}
