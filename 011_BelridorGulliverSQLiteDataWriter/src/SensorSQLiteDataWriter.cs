/*
 * Maps a SensorData record to a dictionary keyed by SensorTableColumns member names, for the
 * LTRSensor table. The map holds identity, parent and ordering columns, model, connection, sensor
 * and serial numbers, area, the bracket and masking-kit flags, power supply output, BACNetID,
 * template and color. One shared writer is created lazily through Instance. SQLiteTable and
 * GetDataDictionary override the base writer's table choice and value mapping.
 */
using System.Collections.Generic;

using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.Gulliver.DataProviderObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class SensorSQLiteDataWriter : SQLiteDataWriterBase
    {
        #region Private Members

        /// <summary>
        /// Static lock shared by every caller of Instance, taken only while the writer has not been
        /// created yet.
        /// </summary>
        private static readonly object objectLock = new object();

        /// <summary>
        /// The single shared writer; null until Instance is first read.
        /// </summary>
        private static SensorSQLiteDataWriter instance;
        #endregion Private Members

        #region Public Methods
        /// <summary>
        /// The outer null test skips the lock once the writer exists. The inner test, repeated
        /// under the lock, stops two threads that both saw null from each building a writer.
        /// </summary>
        public static SensorSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new SensorSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }
        #endregion Public Methods

        #region Public Members
        public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.Sensor;

        #endregion Public Members

        #region Protected Methods
        /// <summary>
        /// The as-cast yields null for a null argument or a non-SensorData object. In that case the
        /// new, empty map is returned rather than null.
        /// </summary>
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            SensorData sensorData = dataObject as SensorData;
            Dictionary<string, object> valueDictionary = new Dictionary<string, object>();
            if (sensorData != null)
            {
                // Keys are enum member names from ToString, so renaming a SensorTableColumns
                // member changes the key. Dictionary.Add throws ArgumentException on a repeated
                // key, so each column may be added only once.
                valueDictionary.Add(SensorTableColumns.ObjectID.ToString(), sensorData.ObjectID);
                valueDictionary.Add(SensorTableColumns.ParentID.ToString(), sensorData.ParentID);
                valueDictionary.Add(SensorTableColumns.ParentType.ToString(), sensorData.ParentType);
                // The key is the enum's ETag spelling, not the property name Etag.
                valueDictionary.Add(SensorTableColumns.Etag.ToString(), sensorData.Etag);
                valueDictionary.Add(SensorTableColumns.SortOrder.ToString(), sensorData.SortOrder);
                valueDictionary.Add(SensorTableColumns.CustomSortOrder.ToString(), sensorData.CustomSortOrder);
                valueDictionary.Add(SensorTableColumns.IRControlGroupID.ToString(), sensorData.IRControlGroupID);
                valueDictionary.Add(SensorTableColumns.ModelInfoID.ToString(), sensorData.ModelInfoId);
                valueDictionary.Add(SensorTableColumns.RefSensorConnection.ToString(), sensorData.RefSensorConnection);
                valueDictionary.Add(SensorTableColumns.SensorNumber.ToString(), sensorData.SensorNumber);
                valueDictionary.Add(SensorTableColumns.Name.ToString(), sensorData.Name);
                valueDictionary.Add(SensorTableColumns.SerialNumber.ToString(), sensorData.SerialNumber);
                valueDictionary.Add(SensorTableColumns.SerialNumberState.ToString(), sensorData.SerialNumberState);
                valueDictionary.Add(SensorTableColumns.RefAreaObjectID.ToString(), sensorData.RefAreaObjectId);
                valueDictionary.Add(SensorTableColumns.UseRecessedMountingBracket.ToString(), sensorData.UseRecessedMountingBracket);
                valueDictionary.Add(SensorTableColumns.UseLensMaskingKit.ToString(), sensorData.UseLensMaskingKit);
                valueDictionary.Add(SensorTableColumns.PowerSupplyOutputAssignedToID.ToString(), sensorData.PowerSupplyOutputAssignedToId);
                valueDictionary.Add(SensorTableColumns.BACnetID.ToString(), sensorData.BACNetID);
                valueDictionary.Add(SensorTableColumns.AssociatedTemplateID.ToString(), sensorData.AssociatedTemplateId);
                valueDictionary.Add(SensorTableColumns.ColorInfo.ToString(), sensorData.ColorInfo);
            }
            return valueDictionary;
        }
        #endregion Protected Methods
    }
}
