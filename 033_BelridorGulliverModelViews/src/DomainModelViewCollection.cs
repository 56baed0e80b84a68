/*
 * Binds a read-only observable collection of domains to domain model views through the shared base
 * collection, adding only a logger accessor.
 */
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.ModelViews
{
    [BelridorLogging]
    public class DomainModelViewCollection : DomainObjectModelViewBase.ModelViewCollectionBase<Domain, DomainModelView>
    {
        /// <summary>
        /// Hands the source and owner to the base constructor unchanged.
        /// </summary>
        public DomainModelViewCollection(BelridorObservableReadOnlyCollection<Domain> domainCollection, DomainObjectModelViewBase ownerModelView)
            : base(domainCollection, ownerModelView)
        {
        }

        /// <summary>
        /// Returns the type's generic logger on each read, with no local caching.
        /// </summary>
        static ILogger<DomainModelViewCollection> Log
        {
            get
            {
                return BelridorLogging<DomainModelViewCollection>.Log;
            }
        }
    }
}
