/*
 * Presents an observable list of fixtures as fixture view models and picks a view model subtype
 * for each fixture. An optional predicate is handed to FilteredModelViewCollection, which applies
 * it. The shorter constructor passes null as the predicate. InstantiateModelView maps each
 * fixture's ObjectType to a typed GetModelView call, with FixtureModelView as the fallback.
 */
using System;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.ModelViews
{
    [BelridorLogging]
    public class FixtureModelViewCollection :
        FilteredModelViewCollection<Fixture, FixtureModelView>
    {
        /// <summary>
        /// What a null predicate means for filtering is decided by FilteredModelViewCollection, not
        /// here.
        /// </summary>
        public FixtureModelViewCollection(BelridorObservableReadOnlyCollection<Fixture> fixtureCollection, DomainObjectModelViewBase ownerModelView)
            : this(fixtureCollection, ownerModelView, null)
        {
        }
        public FixtureModelViewCollection(BelridorObservableReadOnlyCollection<Fixture> fixtureCollection, DomainObjectModelViewBase ownerModelView, Predicate<Fixture> predicate)
            : base(fixtureCollection, ownerModelView, predicate)
        {
        }

        protected override FixtureModelView InstantiateModelView(Fixture domainObject)
        {
            FixtureModelView fixtureModelView = null;
            // A null fixture skips the switch, and the method returns null.
            if (domainObject != null)
            {
                // The choice is keyed on the ObjectType value, not the runtime class. A fixture
                // whose ObjectType is LedFixture therefore gets LedFixtureModelView whatever class
                // it has.
                switch (domainObject.ObjectType)
                {
                    case ObjectType.LedFixture:
                        fixtureModelView = GetModelView<LedFixtureModelView>(domainObject);
                        break;
                    // Both shade ObjectType values fall through to one ShadeFixtureModelView case.
                    case ObjectType.ShadeFixture:
                    case ObjectType.TripleWormDriveShadeFixture:
                        fixtureModelView = GetModelView<ShadeFixtureModelView>(domainObject);
                        break;
                    case ObjectType.BelridorFixture:
                        fixtureModelView = GetModelView<BelridorFixtureModelView>(domainObject);
                        break;
                    case ObjectType.EcosystemEmbeddedFixture:
                        fixtureModelView = GetModelView<EcosystemEmbeddedFixtureModelView>(domainObject);
                        break;
                    case ObjectType.LedClassicFixture:
                        fixtureModelView = GetModelView<LedClassicFixtureModelView>(domainObject);
                        break;
                    case ObjectType.LSIFixture:
                        fixtureModelView = GetModelView<LSIFixtureModelView>(domainObject);
                        break;
                    case ObjectType.LimelightFixture:
                        fixtureModelView = GetModelView<LimelightFixtureModelView>(domainObject);
                        break;
                    // Any ObjectType not listed above gets the plain FixtureModelView, so every
                    // non-null fixture takes some branch.
                    default:
                        fixtureModelView = GetModelView<FixtureModelView>(domainObject);
                        break;
                }
            }            
            return fixtureModelView;
        }

        /// <summary>
        /// Each read of this property fetches the logger from the shared BelridorLogging holder.
        /// </summary>
        private static ILogger<FixtureModelViewCollection> Log => BelridorLogging<FixtureModelViewCollection>.Log;
    }
}
