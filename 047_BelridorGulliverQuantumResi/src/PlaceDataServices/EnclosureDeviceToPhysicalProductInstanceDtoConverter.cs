/*
 * Feeds every enclosure device of the area, from GetAllEnclosureDevices, to the enclosure device
 * data service.
 */
using System.Collections.ObjectModel;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.QuantumResi.PlaceDataServices
{
    public class EnclosureDeviceToPhysicalProductInstanceDtoConverter : BelridorCloudSyncableToPhysicalProductInstanceDtoConverter<EnclosureDevice>
    {
        public EnclosureDeviceToPhysicalProductInstanceDtoConverter(Area area) : base(area) { }

        /// <summary>
        /// Expression-bodied, so the area is queried again on every access, including the base
        /// class's null test and its loop.
        /// </summary>
        public override ReadOnlyCollection<EnclosureDevice> CloudSyncableObjectFetcher => area.GetAllEnclosureDevices();

        public override IPhysicalProductDataService PhysicalProductDataService => PlaceDataServicesContainer.GetEnclosureDeviceDataService();
    }
}
