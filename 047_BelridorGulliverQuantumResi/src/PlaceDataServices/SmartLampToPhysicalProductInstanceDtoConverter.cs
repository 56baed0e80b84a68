/*
 * Feeds the area's smart lamps, read straight from its ObservableSmartLamps collection, to the
 * smart lamp data service from PlaceDataServicesContainer.
 */
using System.Collections.ObjectModel;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.QuantumResi.PlaceDataServices
{
    public class SmartLampToPhysicalProductInstanceDtoConverter : BelridorCloudSyncableToPhysicalProductInstanceDtoConverter<SmartLampBase>
    {
        public SmartLampToPhysicalProductInstanceDtoConverter(Area area) : base(area) { }

        public override ReadOnlyCollection<SmartLampBase> CloudSyncableObjectFetcher => area.ObservableSmartLamps;

        public override IPhysicalProductDataService PhysicalProductDataService => PlaceDataServicesContainer.GetSmartLampDataService();
    }
}
