/*
 * Feeds the area's sensors, from GetAllSensorBases(true), to the sensor data service from
 * PlaceDataServicesContainer.
 */
using System.Collections.ObjectModel;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.QuantumResi.PlaceDataServices
{
    public class SensorToPhysicalProductInstanceDtoConverter : BelridorCloudSyncableToPhysicalProductInstanceDtoConverter<SensorBase>
    {
        public SensorToPhysicalProductInstanceDtoConverter(Area area) : base(area) { }

        public override ReadOnlyCollection<SensorBase> CloudSyncableObjectFetcher => area.GetAllSensorBases(true);

        public override IPhysicalProductDataService PhysicalProductDataService => PlaceDataServicesContainer.GetSensorDataService();
    }
}
