/*
 * Feeds every control station device of the area to the control station device data service from
 * PlaceDataServicesContainer.
 */
using System.Collections.ObjectModel;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.QuantumResi.PlaceDataServices
{
    public class ControlStationDeviceToPhysicalProductInstanceDtoConverter : BelridorCloudSyncableToPhysicalProductInstanceDtoConverter<ControlStationDevice>
    {
        public ControlStationDeviceToPhysicalProductInstanceDtoConverter(Area area) : base(area) { }

        /// <summary>
        /// Called again on each access, so each enumeration of the base class queries the area
        /// afresh.
        /// </summary>
        public override ReadOnlyCollection<ControlStationDevice> CloudSyncableObjectFetcher => area.GetAllControlStationDevices();

        public override IPhysicalProductDataService PhysicalProductDataService => PlaceDataServicesContainer.GetControlStationDeviceDataService();
    }
}
