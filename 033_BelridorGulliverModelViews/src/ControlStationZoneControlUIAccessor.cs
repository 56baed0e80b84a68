/*
 * Exposes the zone control UI placeholders of every device in a control station, held in Data, as
 * one list for binding. The list is fetched from the control station on first read and cached.
 * Setting the cache to null raises a change notification, so bound views read the property again
 * and get a freshly fetched list. Adding a device, or a change to a device's ModelInfo, resets the
 * cache. When a device is removed, its placeholders are taken out of the cached list directly.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// Provides the zone control UI placeholders of all devices of a control station.
    /// </summary>
    public class ControlStationZoneControlUIAccessor : InputOutputAccessor
    {
        /// <summary>
        /// Null means stale: the next read of the property fetches the list from the control
        /// station again.
        /// </summary>
        private ObservableCollection<ZoneControlUIPlaceHolder> allDevicesZoneControlUIPlaceHolderCollection;

        /// <summary>
        /// Subscribes on each device's domain object (device.Device), whereas the Add branch below
        /// subscribes on the device model view itself. Data must be a ControlStationModelView,
        /// otherwise the as-cast yields null and the loop throws.
        /// </summary>
        private void SubscribePropertyChange()
        {
            foreach (DeviceModelViewBase device in (this.Data as ControlStationModelView).DeviceModelViewCollection)
            {
                device.Device.PropertyChanged += new PropertyChangedEventHandler(device_PropertyChanged);
            }
        }

        /// <summary>
        /// The zone control placeholders of the control station's devices; devices added or removed and a
        /// changed ModelInfo reset the list.
        /// </summary>
        public ControlStationZoneControlUIAccessor(ControlStationModelView controlStation, InputOutputOptionType optionType)
            : base(optionType)
        {
            Data = controlStation;
            SubscribePropertyChange();
            controlStation.DeviceModelViewCollection.CollectionChanged += DeviceModelViewCollection_CollectionChanged;
        }

        /// <summary>
        /// Initialize the input output option types 
        /// </summary>
        protected override void InitializeInputOutputOptions()
        {
        }
        /// <summary>
        /// Get all the devices ZCUI Collection
        /// </summary>
        public ObservableCollection<ZoneControlUIPlaceHolder> AllDevicesZoneControlUIPlaceHolderCollection
        {
            get
            {
                if (this.allDevicesZoneControlUIPlaceHolderCollection == null)
                {
                    this.allDevicesZoneControlUIPlaceHolderCollection = ((ControlStationModelView)this.Data).AllDevicesZoneControlUIPlaceHolderCollection;
                }
                return this.allDevicesZoneControlUIPlaceHolderCollection;
            }
            private set
            {
                // Notifies only on a real change, so assigning null twice raises one notification.
                if (value != this.allDevicesZoneControlUIPlaceHolderCollection)
                {
                    this.allDevicesZoneControlUIPlaceHolderCollection = value;
                    this.OnPropertyChanged("AllDevicesZoneControlUIPlaceHolderCollection");
                }
            }
        }

        private void DeviceModelViewCollection_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    {
                        // New devices bring new placeholders, so the cache is dropped rather than
                        // patched.
                        this.AllDevicesZoneControlUIPlaceHolderCollection = null;
                        foreach (DeviceModelViewBase device in e.NewItems)
                        {
                            device.PropertyChanged += new PropertyChangedEventHandler(this.device_PropertyChanged);
                        }
                    }
                    break;

                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    {
                        foreach (DeviceModelViewBase device in e.OldItems)
                        {
                            device.PropertyChanged -= this.device_PropertyChanged;
                            // Matches are gathered first and removed afterwards, because removing
                            // from a collection while enumerating it throws
                            // InvalidOperationException.
                            IList<ZoneControlUIPlaceHolder> toBeRemoved = new List<ZoneControlUIPlaceHolder>();
                            // Reading the property refetches a dropped cache, so this is null only
                            // when the control station itself returns null.
                            if (this.AllDevicesZoneControlUIPlaceHolderCollection != null)
                            {
                                foreach (ZoneControlUIPlaceHolder placeHolder in this.AllDevicesZoneControlUIPlaceHolderCollection)
                                {
                                    if (placeHolder.DeviceModelView == device)
                                    {
                                        toBeRemoved.Add(placeHolder);
                                    }
                                }
                            }
                            foreach (ZoneControlUIPlaceHolder place in toBeRemoved)
                            {
                                this.AllDevicesZoneControlUIPlaceHolderCollection.Remove(place);
                            }
                        }
                    }
                    // Replace, Move and Reset actions are ignored.
                    break;
            }
        }

        /// <summary>
        /// Resets the ZCUI collection whenever the ModelInfo of a device changes
        /// </summary>
        private void device_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only ModelInfo resets the cache; other property changes leave it as is.
            if (e.PropertyName.Equals("ModelInfo"))
            {
                this.AllDevicesZoneControlUIPlaceHolderCollection = null;
            }
        }

        public override object Data
        {
            get;
            protected set;
        }
    }
}
