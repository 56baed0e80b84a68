/*
 * Feeds the area's control stations, from GetAllControlStations, to the control station data
 * service. The devices on those stations go through their own converter.
 */
using System.Collections.ObjectModel;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.QuantumResi.PlaceDataServices
{
    public class ControlStationToPhysicalProductInstanceDtoConverter : BelridorCloudSyncableToPhysicalProductInstanceDtoConverter<ControlStation>
    {
        public ControlStationToPhysicalProductInstanceDtoConverter(Area area) : base(area) { }

        public override ReadOnlyCollection<ControlStation> CloudSyncableObjectFetcher => area.GetAllControlStations();

        public override IPhysicalProductDataService PhysicalProductDataService => PlaceDataServicesContainer.GetControlStationDataService();
    }
}
