/*
 * Feeds the area's line items, read from its ObservableLineItems collection, to the line item data
 * service from PlaceDataServicesContainer.
 */
using System.Collections.ObjectModel;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.QuantumResi.PlaceDataServices
{
    public class LineItemToPhysicalProductInstanceDtoConverter : BelridorCloudSyncableToPhysicalProductInstanceDtoConverter<LineItem>
    {
        public LineItemToPhysicalProductInstanceDtoConverter(Area area) : base(area) { }

        public override ReadOnlyCollection<LineItem> CloudSyncableObjectFetcher => area.ObservableLineItems;

        public override IPhysicalProductDataService PhysicalProductDataService => PlaceDataServicesContainer.GetLineItemDataService();
    }
}
