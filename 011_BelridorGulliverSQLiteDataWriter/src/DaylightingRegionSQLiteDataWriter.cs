/*
 * Maps a daylighting region record onto the daylighting region table: its gain, two sensor
 * references, calibration state, photosensor readings, notes and timestamp. Instance hands out one
 * shared writer, built under a lock on first use, and SQLiteTable reports the target table.
 * GetDataDictionary returns a new column-name/value dictionary for each call, and it is empty when
 * the record is of the wrong type.
 */
using System.Collections.Generic;

using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class DaylightingRegionSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static readonly object objectLock = new object();

        public DaylightingRegionSQLiteDataWriter()
        {
        }

        private static DaylightingRegionSQLiteDataWriter instance = null;
        /// <summary>
        /// The first null test avoids taking the lock on every access. The second test, inside the
        /// lock, keeps this getter from creating a second writer when threads race on first use.
        /// </summary>
        public static DaylightingRegionSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new DaylightingRegionSQLiteDataWriter();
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
                return Belridor.Gulliver.InfoObjects.SQLiteDBInfo.SQLiteTables.DaylightingRegion;
            }
        }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // A failed cast leaves the record null and skips every Add, so the dictionary comes
            // back with no entries.
            DaylightingRegionData daylightingRegionData = dataObject as DaylightingRegionData;

            Dictionary<string, object> propertyValues = new();

            if (daylightingRegionData != null)
            {
                // The first five columns (object ID, parent ID, parent type, Etag, sort order) are
                // the same set most writers here start with. Keys are the column enum member
                // names.
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DaylightingRegionTableColumns.ObjectId.ToString(), daylightingRegionData.ObjectID);
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DaylightingRegionTableColumns.ParentID.ToString(), daylightingRegionData.ParentID);
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DaylightingRegionTableColumns.ParentType.ToString(), daylightingRegionData.ParentType);
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DaylightingRegionTableColumns.Etag.ToString(), daylightingRegionData.Etag);
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DaylightingRegionTableColumns.SortOrder.ToString(), daylightingRegionData.SortOrder);
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DaylightingRegionTableColumns.Name.ToString(), daylightingRegionData.Name);
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DaylightingRegionTableColumns.MasterGain.ToString(), daylightingRegionData.MasterGain);
                // Sensor1ID and Sensor2ID are copied unchanged. This method does not check that
                // they refer to existing sensors.
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DaylightingRegionTableColumns.Sensor1ID.ToString(), daylightingRegionData.Sensor1ID);
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DaylightingRegionTableColumns.Sensor2ID.ToString(), daylightingRegionData.Sensor2ID);
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DaylightingRegionTableColumns.IsCalibrated.ToString(), daylightingRegionData.IsCalibrated);
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DaylightingRegionTableColumns.DaylightingSetPointGainCalibrationType.ToString(), daylightingRegionData.DaylightingSetPointGainCalibrationType);
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DaylightingRegionTableColumns.IsDaylightCurveEstablished.ToString(), daylightingRegionData.IsDaylightCurveEstablished);
                // The off and on photosensor readings go to separate columns and are neither
                // compared nor range-checked here.
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DaylightingRegionTableColumns.PhotoSensorReadingOff.ToString(), daylightingRegionData.PhotoSensorReadingOff);
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DaylightingRegionTableColumns.PhotoSensorReadingOn.ToString(), daylightingRegionData.PhotoSensorReadingOn);
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DaylightingRegionTableColumns.Verify.ToString(), daylightingRegionData.Verify);
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DaylightingRegionTableColumns.Notes.ToString(), daylightingRegionData.Notes);
                // The key comes from the enum member Timestamp, while the value comes from the
                // record's TimeStamp property. A matching record gives seventeen entries in all.
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DaylightingRegionTableColumns.Timestamp.ToString(), daylightingRegionData.TimeStamp);
            }

            return propertyValues;
        }
    }
}
