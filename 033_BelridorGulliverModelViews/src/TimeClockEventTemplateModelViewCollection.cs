/*
 * Presents an observable list of TimeClockEventTemplate objects as TimeClockEventTemplateModelView
 * items. Only the source list and owning view model are passed on, so ModelViewCollectionBase
 * decides how each view model is made.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.ModelViews
{
	[BelridorLogging]
	public class TimeClockEventTemplateModelViewCollection : 
        DomainObjectModelViewBase.ModelViewCollectionBase<TimeClockEventTemplate, TimeClockEventTemplateModelView>
    {

        public TimeClockEventTemplateModelViewCollection(BelridorObservableReadOnlyCollection<TimeClockEventTemplate> timeClockEventTemplateCollection, DomainObjectModelViewBase ownerModelView)
            : base(timeClockEventTemplateCollection, ownerModelView)
        {
        }

		private static ILogger<TimeClockEventTemplateModelViewCollection> Log => BelridorLogging<TimeClockEventTemplateModelViewCollection>.Log;
	}
}
