/*
 * Presents an observable list of occupancy groups as OccupancyGroupModelView items. The class
 * passes the list and owning view model to ModelViewCollectionBase and adds no behaviour of its
 * own.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.ModelViews
{
    [BelridorLogging]
    public class OccupancyGroupModelViewCollection :
        DomainObjectModelViewBase.ModelViewCollectionBase<OccupancyGroup, OccupancyGroupModelView>
    {
        public OccupancyGroupModelViewCollection(BelridorObservableReadOnlyCollection<OccupancyGroup> occupancyGroupCollection, DomainObjectModelViewBase ownerModelView)
            : base(occupancyGroupCollection, ownerModelView)
        {
        }

        private static ILogger<OccupancyGroupModelViewCollection> Log => BelridorLogging<OccupancyGroupModelViewCollection>.Log;
    }
}
