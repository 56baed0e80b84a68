/*
 * Lists a control station's zone-control placeholders whose devices are remote dimmers or
 * switches, filtered from the station's full placeholder collection. The filtered list is cached
 * and dropped whenever the source collection changes. A property change notice then makes bound
 * views read it again, which rebuilds it. The option's header label comes from a localized string.
 */
using System.Linq;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.ModelViews
{
    public class RemoteMaestrosZoneOutputAccessor : InputOutputAccessor
    {
        #region Members

        /// <summary>
        /// Null means stale; the next read of MaestroZoneOutputCollection rebuilds it.
        /// </summary>
        private ObservableCollection<ZoneControlUIPlaceHolder> maestroZoneOutputCollection;
        #endregion

        #region Constructor

        public RemoteMaestrosZoneOutputAccessor(ControlStationModelView controlStation, InputOutputOptionType optionType)
            : base(optionType, GetCustomLabel(controlStation))
        {
            Data = controlStation;
            // This subscription keeps the cache in step with the station's placeholders.
            controlStation.AllDevicesZoneControlUIPlaceHolderCollection.CollectionChanged += AllDevicesZoneControlUIPlaceHolderCollection_CollectionChanged;
        }

        #endregion

        #region Properties

        public ObservableCollection<ZoneControlUIPlaceHolder> MaestroZoneOutputCollection
        {
            get
            {
                if (maestroZoneOutputCollection == null)
                {
                    // A snapshot copied via ToList, keeping placeholders whose device type reports
                    // IsRemoteDimmerOrSwitch.
                    maestroZoneOutputCollection =
                        new ObservableCollection<ZoneControlUIPlaceHolder>
                            ((Data as ControlStationModelView).AllDevicesZoneControlUIPlaceHolderCollection
                        .Where(p => p.DeviceModelView.ControlStationDeviceInfo.ControlStationDeviceType.IsRemoteDimmerOrSwitch()).ToList());
                }
                return maestroZoneOutputCollection;
            }
        }

        void AllDevicesZoneControlUIPlaceHolderCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Any change of any kind discards the cache instead of patching it.
            maestroZoneOutputCollection = null;
            RaisePropertyChangedEvent("MaestroZoneOutputCollection");
        }
        #endregion

        static string GetCustomLabel(ControlStationModelView controlStation)
        {
            return BelridorI18NReader.GetReader().GetInstance().GetString(ControlStationDataLabels.RemoteMaestroZoneOutputHeader);
        }
        #region InputOutputAccessor Implementation

        protected override void InitializeInputOutputOptions()
        {
        }

        public override object Data { get; protected set; }
        #endregion

    }
}
