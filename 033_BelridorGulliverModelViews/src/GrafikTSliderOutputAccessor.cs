/*
 * Offers the zone placeholders of a control station that belong to GrafikTSlider devices. The
 * filtered list is built lazily from the station's AllDevicesZoneControlUIPlaceHolderCollection
 * and cached. Any change to that source discards the cache and raises a change for
 * DeviceZoneOutputCollection, so the next read rebuilds it.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace Belridor.Gulliver.ModelViews
{
    public class GrafikTSliderOutputAccessor : InputOutputAccessor
    {
        #region Local fields
        private ObservableCollection<ZoneControlUIPlaceHolder> deviceZoneOutputCollection;
        #endregion
        #region Constructors
        /// <summary>
        /// Constructor for GrafikT Slider Output
        /// </summary>
        /// <param name="controlStation">control Station</param>
        /// <param name="optionType">Option type</param>
        public GrafikTSliderOutputAccessor(ControlStationModelView controlStation, InputOutputOptionType optionType) : base(optionType)
        {
            this.Data = controlStation;
            // Nothing in this class removes the handler, so the station's collection holds a
            // reference to this accessor for as long as it lives.
            controlStation.AllDevicesZoneControlUIPlaceHolderCollection.CollectionChanged += AllDevicesZoneControlUIPlaceHolderCollection_CollectionChanged;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets DeviceZoneOutputCollection
        /// </summary>
        public ObservableCollection<ZoneControlUIPlaceHolder> DeviceZoneOutputCollection
        {
            get
            {
                // Null means either no list has been built yet or the source has changed since the
                // last build.
                if (deviceZoneOutputCollection == null)
                {
                    deviceZoneOutputCollection = GetFilteredDeviceZoneOutputCollection();
                }
                return deviceZoneOutputCollection;
            }
        }
        #endregion Properties

        #region Private Methods

        /// <summary>
        /// Resets the filtered collection when the ZoneControl PlaceHolder Collection of ControlStation changes
        /// </summary>
        /// <param name="sender">Sender of event</param>
        /// <param name="e">NotifyCollectionChangedEventArgs</param>
        void AllDevicesZoneControlUIPlaceHolderCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The cache is cleared before the notification so that a binding re-reading the
            // property gets a fresh list rather than the stale one.
            deviceZoneOutputCollection = null;
            RaisePropertyChangedEvent("DeviceZoneOutputCollection");
        }

        /// <summary>
        /// Filters All ZoneControl PlaceHolder Collection of ControlStation and adds only the Zone belong to GrafikT Slider to Collection
        /// </summary>
        /// <returns>Filtered ZoneControlUIPlaceHolder Collection</returns>
        private ObservableCollection<ZoneControlUIPlaceHolder> GetFilteredDeviceZoneOutputCollection()
        {
            // Keeps placeholders whose device is of type GrafikTSlider, copied into a new
            // collection, so additions to the source appear here only after the cache is reset.
            // Example: a station with four placeholders, two on a GrafikTSlider, yields a list of
            // two.
            return new ObservableCollection<ZoneControlUIPlaceHolder>((this.Data as ControlStationModelView).AllDevicesZoneControlUIPlaceHolderCollection.Where(p => p.DeviceModelView.ControlStationDeviceInfo.ControlStationDeviceType == InfoObjects.ModelInfo.ControlStationDeviceType.GrafikTSlider).ToList());
        }

        #endregion Private Methods

        #region Methods
        /// <summary>
        /// Method to get Data.
        /// </summary>
        public override object Data { get; protected set; }

        /// <summary>
        /// A method used to configure InputOutputAccessor.
        /// </summary>
        protected override void InitializeInputOutputOptions()
        {
            //No options to be configured.
        }

        #endregion Methods
    }
}
