/*
 * Presents an observable list of HvacDailySchedule objects as HvacDailyScheduleModelView items. It
 * relies wholly on ModelViewCollectionBase to create them. The constructor parameter holds domain
 * schedules, not view models, despite its name.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.ModelViews
{
    [BelridorLogging]
    public class HvacDailyScheduleModelViewCollection :
        DomainObjectModelViewBase.ModelViewCollectionBase<HvacDailySchedule, HvacDailyScheduleModelView>
    {
        public HvacDailyScheduleModelViewCollection(BelridorObservableReadOnlyCollection<HvacDailySchedule> hvacDailyScheduleModelViewCollection, DomainObjectModelViewBase ownerModelView)
            : base(hvacDailyScheduleModelViewCollection, ownerModelView)
        {
        }

		private static ILogger<HvacDailyScheduleModelViewCollection> Log => BelridorLogging<HvacDailyScheduleModelViewCollection>.Log;
	}
}
