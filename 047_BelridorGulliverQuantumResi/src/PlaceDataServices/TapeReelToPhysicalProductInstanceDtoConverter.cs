/*
 * Hands the area itself, as a one-item collection, to the tape reel data service. The converter
 * list uses this as the only converter for the root area.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.QuantumResi.PlaceDataServices
{
    public class TapeReelToPhysicalProductInstanceDtoConverter : BelridorCloudSyncableToPhysicalProductInstanceDtoConverter<Area>
    {
        public TapeReelToPhysicalProductInstanceDtoConverter(Area area) : base(area) { }

        public override ReadOnlyCollection<Area> CloudSyncableObjectFetcher => new List<Area> { area }.AsReadOnly();

        public override IPhysicalProductDataService PhysicalProductDataService => PlaceDataServicesContainer.GetTapeReelDataService();
    }
}
