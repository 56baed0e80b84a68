/*
 * Feeds the area's enclosures, from GetEnclosures, to the enclosure data service. Devices inside
 * the enclosures are converted separately by the enclosure device converter.
 */
using System.Collections.ObjectModel;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.QuantumResi.PlaceDataServices
{
    public class EnclosureToPhysicalProductInstanceDtoConverter : BelridorCloudSyncableToPhysicalProductInstanceDtoConverter<Enclosure>
    {
        public EnclosureToPhysicalProductInstanceDtoConverter(Area area) : base(area) { }

        public override ReadOnlyCollection<Enclosure> CloudSyncableObjectFetcher => area.GetEnclosures();

        public override IPhysicalProductDataService PhysicalProductDataService => PlaceDataServicesContainer.GetEnclosureDataService();
    }
}
