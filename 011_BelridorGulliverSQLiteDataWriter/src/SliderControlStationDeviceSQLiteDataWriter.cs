/*
 * Builds the column values for slider control station devices by reshaping the general
 * control-station-device mapping, and serves them through one shared writer for the
 * SliderControlStationDevice table. GetDataDictionary takes the parent's dictionary, drops the
 * HasDualZoneSliders entry and adds the master slider link.
 */
using System.Collections.Generic;
using InfoObjects = Belridor.Gulliver.InfoObjects;
using DataProviderObjects = Belridor.Gulliver.DataProviderObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class SliderControlStationDeviceSQLiteDataWriter : ControlStationDeviceSQLiteDataWriter
    {

        #region Properties

        /// <summary>
        /// Only the instance field is declared here; the objectLock used in Instance comes from a
        /// base class, so this writer's creation is serialised on that shared object.
        /// </summary>
        private static SliderControlStationDeviceSQLiteDataWriter instance;

        public static SliderControlStationDeviceSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    // Ensure thread safety
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new SliderControlStationDeviceSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        public override InfoObjects.SQLiteDBInfo.SQLiteTables SQLiteTable
        { get { return InfoObjects.SQLiteDBInfo.SQLiteTables.SliderCsd; } }

        #endregion

        #region Private Methods

        /// <summary>
        /// Returns the key value pair dictionary from the data object needed to insert or update into the database
        /// </summary>
        /// <param name="dataObject">IDataobject to read and construct the dictionary object from</param>
        /// <returns>Dictionary of KeyValuePair</returns>
        protected override Dictionary<string, object> GetDataDictionary(DataProviderObjects.IDataObject dataObject)
        {
            DataProviderObjects.SliderControlStationDeviceData SliderControlStationDeviceDataObject = dataObject as DataProviderObjects.SliderControlStationDeviceData;
            Dictionary<string, object> keyValuePairs = base.GetDataDictionary(dataObject); // Base class adds extra fields with base table. removing those here

            // This runs before the type check, so the entry is dropped for every input; Remove
            // simply returns false when the key is absent.
            keyValuePairs.Remove(InfoObjects.SQLiteDBInfo.ControlStationDeviceTableColumns.HasDualZoneSliders.ToString());

            if (SliderControlStationDeviceDataObject != null)
            {
                // For a matching record the count stays the same as the parent's, because
                // MasterSliderID takes the place of the removed entry.
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.SliderCsdTableColumns.MasterSliderID.ToString(), SliderControlStationDeviceDataObject.MasterSliderID);
            }
            return keyValuePairs;
        }

        #endregion

    }
}
