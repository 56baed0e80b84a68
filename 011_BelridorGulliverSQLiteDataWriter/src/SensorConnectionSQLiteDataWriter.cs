/*
 * Supplies the column-value mapping shared by sensor connection writers. It covers identity and
 * ordering columns, the component numbers of the device and communications master, the master's
 * device, both connection numbers and the model info. Because it is abstract it has no Instance or
 * table choice of its own; derived classes pick those and inherit this mapping.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    /// <summary>  
    /// Description: virtual Sensor Connection table writer class. Implements methods to write to Sensor Connection table.
    /// </summary> 
    public abstract class SensorConnectionSQLiteDataWriter : SQLiteDataWriterBase
    {
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // Objects that are not SensorConnectionData, or null, give an empty set, so a derived
            // writer handed the wrong type gets no columns from here.
            SensorConnectionData sensorConnectionData = dataObject as SensorConnectionData;
            Dictionary<string, object> dictionary = new Dictionary<string, object>();

            if (sensorConnectionData != null)
            {         
                dictionary.Add(SQLiteDBInfo.SensorConnectionTableColumns.ID.ToString(), sensorConnectionData.ObjectID);
                dictionary.Add(SQLiteDBInfo.SensorConnectionTableColumns.ParentID.ToString(), sensorConnectionData.ParentID);
                dictionary.Add(SQLiteDBInfo.SensorConnectionTableColumns.ParentType.ToString(), sensorConnectionData.ParentType);  
                dictionary.Add(SQLiteDBInfo.SensorConnectionTableColumns.Etag.ToString(), sensorConnectionData.Etag);
                dictionary.Add(SQLiteDBInfo.SensorConnectionTableColumns.SortOrder.ToString(), sensorConnectionData.SortOrder);                        
                // DEVICECOMPONENTNUMBER and COMMMASTERCOMPONENTNUMBER hold separate values.
                // COMMMASTERDEVICE takes CommMasterDeviceId, and SENSORCONNECTIONNUMBER and
                // PROCESSORSENSORCONNECTIONNUMBER are kept as two distinct columns.
                dictionary.Add(SQLiteDBInfo.SensorConnectionTableColumns.DeviceComponentNumber.ToString(), sensorConnectionData.DeviceComponentNumber);
                dictionary.Add(SQLiteDBInfo.SensorConnectionTableColumns.CommMasterComponentNumber.ToString(), sensorConnectionData.CommMasterComponentNumber);
                dictionary.Add(SQLiteDBInfo.SensorConnectionTableColumns.COMMMASTERDEVICE.ToString(), sensorConnectionData.CommMasterDeviceId);
                dictionary.Add(SQLiteDBInfo.SensorConnectionTableColumns.SensorConnectionNumber.ToString(), sensorConnectionData.SensorConnectionNumber);
                dictionary.Add(SQLiteDBInfo.SensorConnectionTableColumns.ProcessorSensorConnectionNumber.ToString(), sensorConnectionData.ProcessorSensorConnectionNumber);
                dictionary.Add(SQLiteDBInfo.SensorConnectionTableColumns.ModelInfoID.ToString(), sensorConnectionData.ModelInfoId);
            }

            return dictionary;
        }
    }
}
