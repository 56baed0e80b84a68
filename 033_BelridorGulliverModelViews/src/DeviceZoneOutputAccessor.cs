/*
 * Offers a filtered copy of a control station's all-devices zone control UI placeholders, with the
 * control station held in Data. The copy is built on first read and cached. Any change to the
 * source collection drops the cache and raises a notification, so bound views read a rebuilt copy.
 * Which devices are filtered out depends on whether the control station has a QS slider or a DMX
 * device.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// Provides the zone outputs of the devices of a control station.
    /// </summary>
    public class DeviceZoneOutputAccessor : InputOutputAccessor
    {
        private ObservableCollection<ZoneControlUIPlaceHolder> deviceZoneOutputCollection;
        public DeviceZoneOutputAccessor(ControlStationModelView controlStation, InputOutputOptionType optionType)
            : base(optionType)
        {
            this.Data = controlStation;
            // Subscribes to the collection instance the control station returns at this point; the
            // handler stays attached to that instance.
            controlStation.AllDevicesZoneControlUIPlaceHolderCollection.CollectionChanged += new NotifyCollectionChangedEventHandler(AllDevicesZoneControlUIPlaceHolderCollection_CollectionChanged);

        }
    
        /// <summary>
        /// Get the filtered collection
        /// </summary>
        public ObservableCollection<ZoneControlUIPlaceHolder> DeviceZoneOutputCollection
        {
            get
            {
                if (deviceZoneOutputCollection == null)
                {
                    // The field is null here; the method overwrites its parameter and returns the
                    // new list.
                    deviceZoneOutputCollection = GetFilteredDeviceZoneOutputCollection(deviceZoneOutputCollection);
                }
                return deviceZoneOutputCollection;
            }
        }
        private void AllDevicesZoneControlUIPlaceHolderCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Dropping the cache rather than patching it keeps the filter rules in one method.
            deviceZoneOutputCollection = null;
            RaisePropertyChangedEvent("DeviceZoneOutputCollection");
        }
        /// <summary>
        /// Get filtered device collection based on the availability of DMX and QS Slider
        /// </summary>
        private ObservableCollection<ZoneControlUIPlaceHolder> GetFilteredDeviceZoneOutputCollection(ObservableCollection<ZoneControlUIPlaceHolder> deviceZoneOutputCollection)
        {
            var controlStationMV = Data as ControlStationModelView;
            // With a QS slider or DMX device present, only QS slider placeholders are left out;
            // otherwise every placeholder of a remote device type is left out. ToList snapshots
            // the source, so later source changes reach this copy only through a rebuild.
            if (controlStationMV.ControlStation.HasQSSliderDevice || controlStationMV.HasDMXDevice)
            {
                deviceZoneOutputCollection = new ObservableCollection<ZoneControlUIPlaceHolder>(controlStationMV.AllDevicesZoneControlUIPlaceHolderCollection.Where(p => p.DeviceModelView.ControlStationDeviceInfo.ControlStationDeviceType != ControlStationDeviceType.QSSlider).ToList());
            }
            else
            {
                deviceZoneOutputCollection = new ObservableCollection<ZoneControlUIPlaceHolder>(controlStationMV.AllDevicesZoneControlUIPlaceHolderCollection.Where(p => !p.DeviceModelView.ControlStationDeviceInfo.ControlStationDeviceType.IsRemoteDevice()).ToList());
            }
            return deviceZoneOutputCollection;
        }
        /// <summary>
        /// Initialize the input output option type 
        /// </summary>
        protected override void InitializeInputOutputOptions()
        {
        }
        public override object Data
        {
            get;
            protected set;
        }
    }
}
