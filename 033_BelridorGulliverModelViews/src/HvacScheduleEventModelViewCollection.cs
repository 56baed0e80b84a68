/*
 * Presents an observable list of HvacScheduleEvent objects as HvacScheduleEventModelView items. It
 * passes the list and owner to ModelViewCollectionBase with no override of its own. The
 * constructor parameter holds HvacScheduleEvent domain objects, not view models, whatever its name
 * suggests.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.ModelViews
{
    [BelridorLogging]
    public class HvacScheduleEventModelViewCollection :
        DomainObjectModelViewBase.ModelViewCollectionBase<HvacScheduleEvent, HvacScheduleEventModelView>
    {
        public HvacScheduleEventModelViewCollection(BelridorObservableReadOnlyCollection<HvacScheduleEvent> hvacScheduleEventModelViewCollection, DomainObjectModelViewBase ownerModelView)
            : base(hvacScheduleEventModelViewCollection, ownerModelView)
        {
        }

		private static ILogger<HvacScheduleEventModelViewCollection> Log => BelridorLogging<HvacScheduleEventModelViewCollection>.Log;
	}
}
