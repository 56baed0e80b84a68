/*
 * Presents an observable list of FixtureAssignment objects as FixtureAssignmentModelView items.
 * The source list and owning view model go to the base collection, and the InstantiateModelView
 * override turns each assignment into its view model through
 * FixtureAssignmentModelView.GetModelView.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.ModelViews
{
    [BelridorLogging]
    public class FixtureAssignmentModelViewCollection :
        DomainObjectModelViewBase.ModelViewCollectionBase<FixtureAssignment, FixtureAssignmentModelView>
    {
        public FixtureAssignmentModelViewCollection(BelridorObservableReadOnlyCollection<FixtureAssignment> fixtureAssignmentCollection, DomainObjectModelViewBase ownerModelView)
            : base(fixtureAssignmentCollection, ownerModelView)
        {
        }

        protected override FixtureAssignmentModelView InstantiateModelView(FixtureAssignment domainObject)
        {
            FixtureAssignmentModelView fixtureAssignmentModelView = null;
            // A null assignment skips the factory and yields a null entry, so GetModelView never
            // receives null from here.
            if (domainObject != null)
            {
                fixtureAssignmentModelView = FixtureAssignmentModelView.GetModelView(domainObject);
            }
            return fixtureAssignmentModelView;
        }

        /// <summary>
        /// The logger is read from the shared BelridorLogging holder each time this property is
        /// used; it is not stored in a field.
        /// </summary>
        private static ILogger<FixtureAssignmentModelViewCollection> Log => BelridorLogging<FixtureAssignmentModelViewCollection>.Log;
    }
}
