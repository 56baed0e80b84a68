/*
 * Hands the area itself to the fixture assignment data service, so fixture products are worked out
 * once for the whole area.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.QuantumResi.PlaceDataServices
{
    public class CustomFixtureToPhysicalProductInstanceDtoConverter : BelridorCloudSyncableToPhysicalProductInstanceDtoConverter<Area>
    {
        public CustomFixtureToPhysicalProductInstanceDtoConverter(Area area) : base(area) { }

        /// <summary>
        /// Builds a new one-item collection on each access, so the base loop calls the service
        /// exactly once per enumeration.
        /// </summary>
        public override ReadOnlyCollection<Area> CloudSyncableObjectFetcher => new ReadOnlyCollection<Area>(new List<Area> { area });

        public override IPhysicalProductDataService PhysicalProductDataService => PlaceDataServicesContainer.GetFixtureAssignmentDataService();
    }
}
