/*
 * Written here: the two members BallastInputAccessor's constructor and SubscribePropertyChange
 * name and the first commit lacks. InitializeMyself hooks the handlers nothing else subscribes:
 * the link's node collection (AssignedLinkNodes_CollectionChanged), which is first run over the
 * nodes already on the link so their sensor connections are counted, and each ballast device's
 * zone controls (zonecontrol_PropertyChanged). device_PropertyChanged counts again, as
 * SensorAccessorForSensorConnection rebuilds, when a device's ModelInfo changes.
 */
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.ModelViews
{
    public partial class BallastInputAccessor
    {
        private void InitializeMyself()
        {
            associatedLink.LinkNodeModelViewCollection.CollectionChanged += AssignedLinkNodes_CollectionChanged;
            CountSensorConnectionsOnLink();
            foreach (DeviceModelViewBase child in ((DeviceGroupModelViewBase)Data).DeviceModelViewCollection)
            {
                foreach (ZoneControlUI zoneControl in child.Device.GetZoneControlUIs())
                {
                    zoneControl.PropertyChanged += zonecontrol_PropertyChanged;
                }
            }
        }

        private void device_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ModelInfo")
            {
                ResetCounters();
                addedSensorConnections.ForEach(sensorConnection => sensorConnection.ObservableSensorSensorConnectionAssociations.CollectionChanged -= SensorCollection_CollectionChanged);
                addedSensorConnections.Clear();
                CountSensorConnectionsOnLink();
                BuildBallastCollection();
            }
        }

        private void CountSensorConnectionsOnLink()
        {
            AssignedLinkNodes_CollectionChanged(associatedLink.LinkNodeModelViewCollection,
                new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, associatedLink.LinkNodeModelViewCollection.ToList()));
        }
    }
}
