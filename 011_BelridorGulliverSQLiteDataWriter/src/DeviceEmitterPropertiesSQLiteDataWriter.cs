/*
 * Maps a device emitter properties record to the device emitter properties table. After the common
 * identity and ordering columns, it writes component and comm master references, brightness trims
 * and minimum, power-on type, intensity, chromaticity, vibrancy, warm dim curve, color temperature
 * and Xid. Instance provides one shared writer, and GetDataDictionary builds a fresh dictionary
 * per call. A record of any other type gives an empty dictionary.
 */
using System.Collections.Generic;

using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class DeviceEmitterPropertiesSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static readonly object objectLock = new object();

        public DeviceEmitterPropertiesSQLiteDataWriter()
        {
        }

        private static DeviceEmitterPropertiesSQLiteDataWriter instance = null;
        /// <summary>
        /// The outer test avoids locking once the writer exists. The inner test, inside the lock,
        /// keeps a race on first access from creating two writers through this getter.
        /// </summary>
        public static DeviceEmitterPropertiesSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new DeviceEmitterPropertiesSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        public override Belridor.Gulliver.InfoObjects.SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get
            {
                // This table identifier is fixed and independent of the record being mapped.
                return Belridor.Gulliver.InfoObjects.SQLiteDBInfo.SQLiteTables.DeviceEmitterProperties;
            }
        }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // Null or another type makes this null, and the method then returns with no entries.
            DeviceEmitterPropertiesData deviceEmitterPropertiesData = dataObject as DeviceEmitterPropertiesData;

            Dictionary<string, object> propertyValues = new();

            if (deviceEmitterPropertiesData != null)
            {
                // Keys are column enum member names. Add throws on a duplicate key, so each member
                // may be used once.
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DeviceEmitterPropertiesTableColumns.ObjectId.ToString(), deviceEmitterPropertiesData.ObjectID);
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DeviceEmitterPropertiesTableColumns.ParentID.ToString(), deviceEmitterPropertiesData.ParentID);
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DeviceEmitterPropertiesTableColumns.ParentType.ToString(), deviceEmitterPropertiesData.ParentType);
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DeviceEmitterPropertiesTableColumns.Etag.ToString(), deviceEmitterPropertiesData.Etag);
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DeviceEmitterPropertiesTableColumns.SortOrder.ToString(), deviceEmitterPropertiesData.SortOrder);
                // The component number, comm master component number and comm master device ID are
                // three separate values, copied without any cross-check.
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DeviceEmitterPropertiesTableColumns.DeviceComponentNumber.ToString(), deviceEmitterPropertiesData.DeviceComponentNumber);
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DeviceEmitterPropertiesTableColumns.CommMasterComponentNumber.ToString(), deviceEmitterPropertiesData.CommMasterComponentNumber);
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DeviceEmitterPropertiesTableColumns.CommMasterDeviceID.ToString(), deviceEmitterPropertiesData.CommMasterDeviceID);
                // High-end trim, low-end trim and minimum brightness are written as given, without
                // comparison or range checks.
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DeviceEmitterPropertiesTableColumns.HighEndBrightnessTrim.ToString(), deviceEmitterPropertiesData.HighEndBrightnessTrim);
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DeviceEmitterPropertiesTableColumns.LowEndBrightnessTrim.ToString(), deviceEmitterPropertiesData.LowEndBrightnessTrim);
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DeviceEmitterPropertiesTableColumns.MinimumBrightness.ToString(), deviceEmitterPropertiesData.MinimumBrightness);
                // The PowerOnLevelType column takes its value from the record's PowerOnStateType
                // property, so the key and the property name differ.
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DeviceEmitterPropertiesTableColumns.PowerOnLevelType.ToString(), deviceEmitterPropertiesData.PowerOnStateType);
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DeviceEmitterPropertiesTableColumns.IntensityLevel.ToString(), deviceEmitterPropertiesData.IntensityLevel);
                // The ChromaticityX and ChromaticityY keys take their values from the
                // Chromaticity_X and Chromaticity_Y properties.
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DeviceEmitterPropertiesTableColumns.ChromaticityX.ToString(), deviceEmitterPropertiesData.Chromaticity_X);
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DeviceEmitterPropertiesTableColumns.ChromaticityY.ToString(), deviceEmitterPropertiesData.Chromaticity_Y);
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DeviceEmitterPropertiesTableColumns.Vibrancy.ToString(), deviceEmitterPropertiesData.Vibrancy);
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DeviceEmitterPropertiesTableColumns.IsAutoVibrancyOn.ToString(), deviceEmitterPropertiesData.IsAutoVibrancyOn);
                // The WarmDimCurveId key takes its value from the WarmDimCurveID property.
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DeviceEmitterPropertiesTableColumns.WarmDimCurveId.ToString(), deviceEmitterPropertiesData.WarmDimCurveID);
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DeviceEmitterPropertiesTableColumns.ColorTemperature.ToString(), deviceEmitterPropertiesData.ColorTemperature);
                // A matching record yields twenty entries, with Xid added last.
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DeviceEmitterPropertiesTableColumns.Xid.ToString(), deviceEmitterPropertiesData.Xid);
            }

            return propertyValues;
        }
    }
}
