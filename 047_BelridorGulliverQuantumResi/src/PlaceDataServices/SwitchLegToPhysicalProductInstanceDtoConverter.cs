/*
 * Feeds each switch leg of the area, from GetSwitchLegs, to the switch leg data service that
 * PlaceDataServicesContainer supplies.
 */
using System.Collections.ObjectModel;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.QuantumResi.PlaceDataServices
{
    public class SwitchLegToPhysicalProductInstanceDtoConverter : BelridorCloudSyncableToPhysicalProductInstanceDtoConverter<SwitchLeg>
    {
        public SwitchLegToPhysicalProductInstanceDtoConverter(Area area) : base(area) { }

        public override ReadOnlyCollection<SwitchLeg> CloudSyncableObjectFetcher => area.GetSwitchLegs();

        public override IPhysicalProductDataService PhysicalProductDataService => PlaceDataServicesContainer.GetSwitchLegDataService();
    }
}
