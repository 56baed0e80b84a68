/*
 * Written here: the row builder SensorAccessorForSensorConnection calls and the first commit
 * lacks, in the form of SensorAccessorForDeviceSensorAssociation's builder of the same name, over
 * sensor connections instead of device-sensor associations: one row per sensor on each wireless
 * connection of each device (indexed 1, 2, 3 through the whole list), every connection slot kept
 * as a sensor/connection pair under its sensor-type key for the counts, one empty row per device
 * that still has a wireless connection without sensors, and sensorConnection_CollectionChanged
 * hooked to each connection's sensors, which nothing else subscribes.
 */
using System.Linq;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.ModelViews
{
  public partial class SensorAccessorForSensorConnection
  {
    private void CreateWirelessSensorAssignmentCollectionForWirelessWithAnEmptyRow()
    {
      foreach (DeviceModelViewBase device in ((DeviceGroupModelViewBase)this.Data).DeviceModelViewCollection)
      {
        foreach (SensorConnectionModelViewBase connection in device.SensorConnectionModelViewCollection.Where(sc => sc.SensorConnectionDetailInfo.SensorTypes.IsWireless()))
        {
          foreach (SensorModelView sensor in connection.SensorModelViewCollection.ToList())
          {
            var assignment = new WirelessSensorConnectionAssignment(device, sensor, connection);
            this.wirelessSensorAssignmentCollection.Add(assignment);
            assignment.Index = this.wirelessSensorAssignmentCollection.Count;
            SensorAccessorUtilityMethods.InitializeDictionary(ref this.allSensorConnections, connection.SensorConnectionDetailInfo.SensorTypes, new System.Collections.Generic.KeyValuePair<SensorModelView, SensorConnectionModelViewBase>(sensor, connection));
          }
          if (connection.SensorModelViewCollection.Count == 0)
          {
            SensorAccessorUtilityMethods.InitializeDictionary(ref this.allSensorConnections, connection.SensorConnectionDetailInfo.SensorTypes, new System.Collections.Generic.KeyValuePair<SensorModelView, SensorConnectionModelViewBase>(null, connection));
          }
          connection.SensorModelViewCollection.CollectionChanged -= this.sensorConnection_CollectionChanged;
          connection.SensorModelViewCollection.CollectionChanged += this.sensorConnection_CollectionChanged;
        }

        if (device.SensorConnectionModelViewCollection.Any(sc => sc.SensorConnectionDetailInfo.SensorTypes.IsWireless() && sc.SensorModelViewCollection.Count == 0))
        {
          var emptyRow = new WirelessSensorConnectionAssignment(device, null, new SensorConnectionModelViewBase());
          this.wirelessSensorAssignmentCollection.Add(emptyRow);
          emptyRow.Index = this.wirelessSensorAssignmentCollection.Count;
        }
      }
    }
  }
}
