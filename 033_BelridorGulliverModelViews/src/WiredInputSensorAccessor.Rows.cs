/*
 * Written here: the members WiredInputSensorAccessor names and the first commit lacks.
 * UpdateWiredDevicePlaceHolderForEsnSensorConnections adds the rows of one sensor connection
 * under the group number it is given, as the accessor's other builders do (an unassigned row keyed
 * by null, or one row per associated sensor keyed by that sensor), and hooks
 * SensorModelViewCollection_CollectionChanged, which nothing else subscribes, to the connection's
 * sensor associations. CreateInputWiredSensorConnectionsForEnclosure numbers the first count
 * connections of a device 1, 2, 3 that way and listens to the device; a change of its sensor
 * connections drops the list for a rebuild, as a new ModelInfo does (OnDispose unsubscribes).
 * Group numbers for rows that do not carry their own come from the input's displayed number
 * (SensorConnectionDisplayNumber), or from the enclosure's input rows when they number it.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Belridor.Gulliver.ModelViews.Utilities;

namespace Belridor.Gulliver.ModelViews
{
    public partial class WiredInputSensorAccessor
    {
        private void CreateInputWiredSensorConnectionsForEnclosure(int count, DeviceModelViewBase deviceModelView)
        {
            for (int i = 0; i < count && i < deviceModelView.SensorConnectionModelViewCollection.Count; i++)
            {
                UpdateWiredDevicePlaceHolderForEsnSensorConnections(deviceModelView.SensorConnectionModelViewCollection[i], (i + 1).ToString());
            }
            deviceModelView.PropertyChanged -= device_PropertyChanged;
            deviceModelView.PropertyChanged += device_PropertyChanged;
            deviceModelView.UnsubscribeForSensorConnectionCollectionChangeEvent(SensorConnectionModelViewCollection_CollectionChanged);
            deviceModelView.SubscribeForSensorConnectionCollectionChangeEvent(SensorConnectionModelViewCollection_CollectionChanged);
        }

        private void UpdateWiredDevicePlaceHolderForEsnSensorConnections(SensorConnectionModelViewBase sensorConnectionModelView, string groupNumber)
        {
            sensorConnectionModelView.SensorSensorConnectionAssociationModelViewCollection.CollectionChanged -= SensorModelViewCollection_CollectionChanged;
            sensorConnectionModelView.SensorSensorConnectionAssociationModelViewCollection.CollectionChanged += SensorModelViewCollection_CollectionChanged;
            if (sensorConnectionModelView.SensorSensorConnectionAssociationModelViewCollection.Count == 0)
            {
                wiredInputSensorConnectionCollection.Add(new BelridorKeyValuePair<object, WiredDevicePlaceholder>(null,
                    new WiredDevicePlaceholder(sensorConnectionModelView, (SensorSensorConnectionAssociationModelView)null, groupNumber)));
                return;
            }
            foreach (SensorSensorConnectionAssociationModelView sensorSensorConnection in sensorConnectionModelView.SensorSensorConnectionAssociationModelViewCollection)
            {
                wiredInputSensorConnectionCollection.Add(new BelridorKeyValuePair<object, WiredDevicePlaceholder>((SensorModelView)sensorSensorConnection.ParentModelView,
                    new WiredDevicePlaceholder(sensorConnectionModelView, sensorSensorConnection, groupNumber)));
            }
        }

        private void SensorConnectionModelViewCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            wiredInputSensorConnectionCollection = null;
            RaisePropertyChangedEvent("WiredInputSensorConnectionCollection");
        }
    }

    public partial class SensorConnectionModelViewBase
    {
        /// <summary>
        /// The name the input is shown under: the connection's own name.
        /// </summary>
        public string DisplayName => this.Name;
    }

    /// <summary>
    /// A device that is a member of a device group; WiredInputSensorAccessor numbers its inputs
    /// through the group (GetGroupNumberAndDisplayNameFromSensorConnection).
    /// </summary>
    public abstract class DeviceMemberModelView : DeviceModelViewBase
    {
    }

    public static class WiredInputSensorConnectionNumbers
    {
        public static int GetGroupNumberFromSensorConnection(this ControlStationModelView controlStation, SensorConnectionModelViewBase sensorConnection)
        {
            return (int)sensorConnection.SensorConnectionDisplayNumber;
        }

        public static BelridorKeyValuePair<int, string> GetGroupNumberAndDisplayNameFromSensorConnection(this ControlStationModelView controlStation, SensorConnectionModelViewBase sensorConnection)
        {
            return new BelridorKeyValuePair<int, string>(controlStation.GetGroupNumberFromSensorConnection(sensorConnection), sensorConnection.DisplayName);
        }

        public static int GetGroupNumberFromSensorConnection(this IEnumerable<KeyValuePair<object, WiredDevicePlaceholder>> inputSensorConnections, SensorConnectionModelViewBase sensorConnection)
        {
            WiredDevicePlaceholder row = inputSensorConnections.Select(pair => pair.Value).FirstOrDefault(placeholder => placeholder != null && sensorConnection.Equals(placeholder.SensorConnectionModelViewBase));
            return row != null && int.TryParse(row.GroupNumber, out int groupNumber) ? groupNumber : (int)sensorConnection.SensorConnectionDisplayNumber;
        }

        public static BelridorKeyValuePair<int, string> GetGroupNumberAndDisplayNameFromSensorConnection(this IEnumerable<KeyValuePair<object, WiredDevicePlaceholder>> inputSensorConnections, SensorConnectionModelViewBase sensorConnection)
        {
            return new BelridorKeyValuePair<int, string>(inputSensorConnections.GetGroupNumberFromSensorConnection(sensorConnection), sensorConnection.DisplayName);
        }
    }
}
