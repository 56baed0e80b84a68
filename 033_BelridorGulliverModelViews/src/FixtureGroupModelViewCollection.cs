/*
 * Presents an observable list of fixture groups as FixtureGroupModelView items. The class only
 * hands the source list and owning view model to ModelViewCollectionBase and defines no factory
 * override, so the base decides how each view model is made.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.ModelViews
{
	[BelridorLogging]
    public class FixtureGroupModelViewCollection :
        DomainObjectModelViewBase.ModelViewCollectionBase<FixtureGroup, FixtureGroupModelView>
    {
        public FixtureGroupModelViewCollection(BelridorObservableReadOnlyCollection<FixtureGroup> fixtureGroupCollection, DomainObjectModelViewBase ownerModelView)
            : base(fixtureGroupCollection, ownerModelView)
        {
        }

		private static ILogger<FixtureGroupModelViewCollection> Log => BelridorLogging<FixtureGroupModelViewCollection>.Log;
	}
}
